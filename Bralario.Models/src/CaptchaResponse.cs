/*
 * Deserialisation target for a captcha verification reply, mapping the JSON "success" and
 * "error-codes" fields.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Bralario.Models
{
    public class CaptchaResponse
    {
        [JsonProperty("success")] public bool Success { get; set; }

        [JsonProperty("error-codes")] public List<string> ErrorCodes { get; set; }
    }
}
