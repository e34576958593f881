// Stand-in for RazorEngine.Templating.TemplateBase: the base class every compiled template
// derives from. Model is dynamic, so a template reads any model's members; @value output is
// HTML-encoded, and a layout named in Layout wraps the output through RenderBody.
using System;
using System.Globalization;
using System.IO;
using System.Net;

namespace RazorEngine.Templating
{
    /// <summary>
    /// Text that is written out as it stands, without HTML encoding.
    /// </summary>
    public interface IEncodedString
    {
        string ToEncodedString();
    }

    public class RawString : IEncodedString
    {
        private readonly string _value;

        public RawString(string value)
        {
            _value = value;
        }

        public string ToEncodedString()
        {
            return _value ?? string.Empty;
        }

        public override string ToString()
        {
            return ToEncodedString();
        }
    }

    public abstract class TemplateBase
    {
        private StringWriter _writer;
        private string _body;

        public dynamic Model { get; set; }

        /// <summary>
        /// The name of the compiled layout that wraps this template's output, if any.
        /// </summary>
        public string Layout { get; set; }

        public abstract void Execute();

        /// <summary>
        /// Runs the template and returns what it wrote; body is what RenderBody gives a layout.
        /// </summary>
        internal string Run(object model, string body)
        {
            _writer = new StringWriter(CultureInfo.InvariantCulture);
            _body = body;
            Model = model;
            Execute();
            return _writer.ToString();
        }

        public IEncodedString RenderBody()
        {
            return new RawString(_body);
        }

        public IEncodedString Raw(object value)
        {
            return new RawString(value?.ToString());
        }

        public void Write(object value)
        {
            WriteTo(_writer, value);
        }

        public void WriteLiteral(string literal)
        {
            WriteLiteralTo(_writer, literal);
        }

        public static void WriteTo(TextWriter writer, object value)
        {
            if (value == null)
            {
                return;
            }
            var encoded = value as IEncodedString;
            writer.Write(encoded != null ? encoded.ToEncodedString() : WebUtility.HtmlEncode(Convert.ToString(value, CultureInfo.CurrentCulture)));
        }

        public static void WriteLiteralTo(TextWriter writer, string literal)
        {
            if (literal != null)
            {
                writer.Write(literal);
            }
        }

        /// <summary>
        /// An attribute whose value holds code, e.g. href="@Model.Link". Each value is a tuple of
        /// (its prefix and position, the value and position, whether it is literal text). A lone
        /// null or false value drops the attribute, and a lone true writes the attribute's name.
        /// </summary>
        public void WriteAttribute(string name, Tuple<string, int> prefix, Tuple<string, int> suffix, params object[] values)
        {
            if (values.Length == 1)
            {
                var single = AttributeValue(values[0]);
                if (single.Item2 == null || (single.Item2 is bool && !(bool)single.Item2))
                {
                    return;
                }
                if (single.Item2 is bool)
                {
                    WriteLiteral(prefix.Item1);
                    WriteLiteral(single.Item1);
                    WriteLiteral(name);
                    WriteLiteral(suffix.Item1);
                    return;
                }
            }

            WriteLiteral(prefix.Item1);
            foreach (var value in values)
            {
                var part = AttributeValue(value);
                if (part.Item2 == null)
                {
                    continue;
                }
                WriteLiteral(part.Item1);
                if (part.Item3)
                {
                    WriteLiteral(Convert.ToString(part.Item2, CultureInfo.CurrentCulture));
                }
                else
                {
                    Write(part.Item2);
                }
            }
            WriteLiteral(suffix.Item1);
        }

        private static Tuple<string, object, bool> AttributeValue(object value)
        {
            dynamic tuple = value;
            string valuePrefix = tuple.Item1.Item1;
            object content = tuple.Item2.Item1;
            bool literal = tuple.Item3;
            return Tuple.Create(valuePrefix, content, literal);
        }
    }
}
