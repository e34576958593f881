/*
 * Offers TemplateBuilder-style render methods that run Razor elsewhere instead of locally. Each
 * method posts the template name, model JSON, model type, layout and includes as JSON to a
 * rendering service, and returns the result of that POST. The service's base address comes from
 * the NetFrameworkMicroServiceURL app setting.
 */
using System.Collections.Generic;
using System.Configuration;
using Bralario.Resources;
using Bralario.Resources.EmailTemplates;

namespace Bralario.Infrastructure
{
    public static class TemplateBuilderProxy//this is the client and is only here to make the interface compatible with TemplateBuilder
    {
        private static string GetNetFrameworkMicroServiceURL()
        {
            return ConfigurationManager.AppSettings["NetFrameworkMicroServiceURL"];
        }

        public static string RenderFromResourceWithIncludes(string templateName, string modelJson, EmailModelType emailModelType, string layoutName=null, List<string> includes = null)
        {
            var microService = GetNetFrameworkMicroServiceURL();

            // With base X this yields "X/api//RenderEmail/RenderFromResourceWithIncludes". The
            // last segment names the remote render method.
            string url = microService + "/api/" + "/" + "RenderEmail" + "/" + "RenderFromResourceWithIncludes";

            var payLoad = new{templateName = templateName, modelJson = modelJson, emailModelType = emailModelType, layoutName = layoutName, includes = includes };
            return RestUtils.DoPost("a", url, payLoad.ToJson());

        }

        public static string RenderFromResource(string templateName, string modelJson, EmailModelType emailModelType, string layoutName = null)
        {
            var microService = GetNetFrameworkMicroServiceURL();

            // Same URL pattern, ending in RenderFromResource, and the payload carries no includes.
            string url = microService + "/api/" + "/" + "RenderEmail" + "/" + "RenderFromResource";

            var payLoad = new { templateName = templateName, modelJson = modelJson, emailModelType = emailModelType, layoutName = layoutName };
            return RestUtils.DoPost("a", url, payLoad.ToJson());

        }
    }
}
