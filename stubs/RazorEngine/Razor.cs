// Stand-in for RazorEngine's static Razor class: Compile keeps a compiled template (a layout or
// an include) under a name, Parse compiles a template (once per cache name) and renders it with
// a model, wrapping the output in the layout the template names.
using System;
using System.CodeDom.Compiler;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Web.Razor;
using Microsoft.CSharp;
using RazorEngine.Templating;

namespace RazorEngine
{
    public static class Razor
    {
        private static readonly ConcurrentDictionary<string, Type> _templates = new ConcurrentDictionary<string, Type>();

        public static void Compile(string template, string name)
        {
            _templates[name] = CompileTemplate(template);
        }

        /// <summary>
        /// A template already compiled under cacheName is reused as it is, even when the text
        /// given differs.
        /// </summary>
        public static string Parse(string template, object model, string cacheName)
        {
            var type = cacheName == null ? CompileTemplate(template) : _templates.GetOrAdd(cacheName, n => CompileTemplate(template));
            return Render(type, model, null);
        }

        private static string Render(Type type, object model, string body)
        {
            var instance = (TemplateBase)Activator.CreateInstance(type);
            var output = instance.Run(model, body);
            if (string.IsNullOrEmpty(instance.Layout))
            {
                return output;
            }

            Type layout;
            if (!_templates.TryGetValue(instance.Layout, out layout))
            {
                throw new InvalidOperationException($"The layout '{instance.Layout}' has not been compiled.");
            }
            return Render(layout, model, output);
        }

        private static Type CompileTemplate(string template)
        {
            var className = "Template_" + Guid.NewGuid().ToString("N");
            var host = new RazorEngineHost(new CSharpRazorCodeLanguage())
            {
                DefaultBaseClass = typeof(TemplateBase).FullName,
                DefaultNamespace = "RazorEngine.Compiled",
                DefaultClassName = className
            };
            host.NamespaceImports.Add("System");
            host.NamespaceImports.Add("System.Linq");
            host.NamespaceImports.Add("System.Collections.Generic");

            var generated = new RazorTemplateEngine(host).GenerateCode(new StringReader(template ?? string.Empty));
            if (!generated.Success)
            {
                throw new InvalidOperationException("Template parse errors: " + string.Join("; ", generated.ParserErrors.Select(e => e.ToString())));
            }

            // Only these five assemblies are referenced, so a template can use only types from
            // them. RazorEngine instead references every non-dynamic assembly loaded in the app
            // domain, so a template that compiles under it may fail here.
            var parameters = new CompilerParameters { GenerateInMemory = true, GenerateExecutable = false };
            parameters.ReferencedAssemblies.Add(typeof(object).Assembly.Location);
            parameters.ReferencedAssemblies.Add(typeof(Uri).Assembly.Location);
            parameters.ReferencedAssemblies.Add(typeof(Enumerable).Assembly.Location);
            parameters.ReferencedAssemblies.Add(typeof(Microsoft.CSharp.RuntimeBinder.Binder).Assembly.Location);
            parameters.ReferencedAssemblies.Add(typeof(TemplateBase).Assembly.Location);

            using (var provider = new CSharpCodeProvider())
            {
                var results = provider.CompileAssemblyFromDom(parameters, generated.GeneratedCode);
                if (results.Errors.HasErrors)
                {
                    throw new InvalidOperationException("Template compile errors: " + string.Join("; ", results.Errors.Cast<CompilerError>().Where(e => !e.IsWarning).Select(e => e.ErrorText)));
                }
                return results.CompiledAssembly.GetType("RazorEngine.Compiled." + className, true);
            }
        }
    }
}
