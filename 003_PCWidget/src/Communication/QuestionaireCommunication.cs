/*
 * Decides whether a survey is available by making two HTTP GET requests. The first fetches a JSON
 * configuration that names a source URL. The second calls that URL with the environment, user id,
 * region and device list filled into its query, then reads the reply. Request errors, unreadable
 * JSON and missing fields all end as false rather than as an exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;
using PCWidget.Model;
using System.Text.Json.Nodes;
using PCWidget.View;
using System.Web;

namespace PCWidget.Communication
{
    public class QuestionaireCommunication
    {
        private static readonly string GetWindowInfoUrl = "https://mds.ads.example/csx/csxwin/def/0000/0190/A5A5/E661/APP_ID_PLACEHOLDER/json/win";
        private static readonly string envTarget = "prod";

        public static async Task<bool> HasActiveSurvey(IEnumerable<string> deviceNames)
        {
            // Device names are joined with commas, so ["A", "B"] becomes "A,B"; an empty sequence
            // gives an empty string.
            string deviceList = string.Join(',', deviceNames);
            HttpResponseMessage? response = await GetQuestionnaireInfo(GetWindowInfoUrl);
            if (response is not null)
            {
                if (response.IsSuccessStatusCode)
                {
                    if (TryJsonDeserialize<WindowInfoResponse>(await response.Content.ReadAsStringAsync(), out var windowInfoResponse))
                    {
                        // Only the first function's sourceUrl is used; a missing link anywhere in
                        // the chain ends in false.
                        var sourceUrl = windowInfoResponse?.windowInfo?.functions?.function?.FirstOrDefault()?.param?.sourceUrl;
                        if (sourceUrl is not null)
                        {
                            var values = new Dictionary<string, string>
                            {
                                { "env", envTarget },
                                { "user_gid", RegistryData.UUID.ToString() },
                                { "geo_country", Logger.TwoLetterISORegionName },
                                { "inzonehub_device_list", deviceList }
                            };

                            HttpResponseMessage? adResponse = await GetQuestionnaireInfo(ParameterSubstitutionGenerateURL(sourceUrl, values));
                            if (adResponse is not null)
                            {
                                if (adResponse.IsSuccessStatusCode)
                                {
                                    if (TryJsonDeserialize<GetAdResponse>(await adResponse.Content.ReadAsStringAsync(), out var adResponseJson))
                                    {
                                        // An error object means a survey is available unless its
                                        // code is the no-ads code; without an error, one or more
                                        // ads means true.
                                        if (adResponseJson.error is not null)
                                        {
                                            return !(adResponseJson.error.code == "SONY_NOADS");
                                        }
                                        else
                                        {
                                            return adResponseJson.ads?.Count > 0;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Returns true whenever parsing does not throw, so result can still be null, for example
        /// for the JSON text null; only the three listed exception types are caught.
        /// </summary>
        private static bool TryJsonDeserialize<T>(string json, out T? result)
        {
            try
            {
                result = JsonSerializer.Deserialize<T>(json);
                return true;
            }
            catch (JsonException) { }
            catch (ArgumentNullException) { }
            catch (NotSupportedException) { }

            result = default;
            return false;
        }

        private static async Task<HttpResponseMessage?> GetQuestionnaireInfo(string url)
        {
            try
            {
                // A new client for each request, with a 30-second timeout; any exception, timeouts
                // included, is logged and turned into null.
                using (HttpClient httpClient = new(new CustomHttpClientHandler()))
                {
                    httpClient.Timeout = TimeSpan.FromSeconds(30);
                    return await httpClient.GetAsync(url);
                }
            }
            catch (Exception ex)
            {
                Logger.Current.Exception(ex);
                return null;
            }
        }

        /// <summary>
        /// Each value first replaces the first query parameter whose value is exactly ${key};
        /// failing that, it overwrites a parameter named key or is appended. Parameters whose value
        /// still contains ${ are then dropped. Example: ?e=${env}&amp;x=${other} with env=prod
        /// gives e=prod, x is removed, and user_gid and the other values are appended.
        /// </summary>
        private static string ParameterSubstitutionGenerateURL(string url, IDictionary<string, string> values)
        {
            var ub = new UriBuilder(url);
            var query = HttpUtility.ParseQueryString(ub.Query);

            foreach (var value in values)
            {
                var placeholder = "${" + value.Key + "}";

                var paramKey = query.AllKeys.FirstOrDefault(x => query[x] == placeholder);
                if (paramKey is not null)
                {
                    query[paramKey] = value.Value;
                }
                else if (query.AllKeys.Contains(value.Key))
                {
                    query[value.Key] = value.Value;
                }
                else
                {
                    query.Add(value.Key, value.Value);
                }
            }

            // Keys are copied to an array because the loop removes entries from the collection it
            // reads.
            foreach (var key in query.AllKeys.ToArray())
            {
                if (query[key] != null && query[key].Contains("${"))
                {
                    query.Remove(key);
                }
            }

            // The collection from ParseQueryString URL-encodes values in ToString, so commas and
            // spaces in the device list are escaped.
            ub.Query = query.ToString();

            return ub.Uri.ToString();
        }
    }
}
