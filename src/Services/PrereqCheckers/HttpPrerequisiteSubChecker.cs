/*
 * Probes Url with a single web request and maps the outcome to a status for each subclass. A
 * normal response succeeds with the status code name, and an HTTP error response succeeds only if
 * its body contains ALREADY_REGISTERED_RESPONSE. Other web failures warn, and any other exception
 * is a run failure.
 */
using dordaNix.i18n;
using System;
using System.IO;
using System.Net;

namespace dordaNix.Services.PrereqCheckers
{
    abstract class HttpPrerequisiteSubChecker : PrerequisiteSubChecker
    {
        private const string ALREADY_REGISTERED_RESPONSE = "Already registered";
        public abstract string Url { get; }

        public override CheckStatus GetStatus()
        {
            HttpStatusCode statusCode;

            try
            {
                // GetResponse throws WebException for error status codes, so reaching the next
                // line means a success code such as 200, shown as "OK".
                using var response = (HttpWebResponse)WebRequest.Create(Url).GetResponse();
                statusCode = response.StatusCode;
            }
            catch (WebException ex)
            {
                // A missing response object means the request never got an HTTP reply, for
                // instance after a name or connection failure.
                if (ex.Response == null)
                {
                    return new CheckStatusWarning
                    {
                        actual = English.ERROR,
                        error = ex.ToString()
                    };
                }
                using (var reader = new StreamReader(ex.Response.GetResponseStream()))
                {
                    string endResponse = reader.ReadToEnd();
                    if(!endResponse.Contains(ALREADY_REGISTERED_RESPONSE))
                    {
                        return new CheckStatusWarning
                        {
                            actual = English.ERROR,
                            error = ex.ToString()
                        };
                    }
                    // The whole body becomes the actual text here.
                    return new CheckStatusSuccess
                    {
                        actual = endResponse
                    };
                }
            }
            catch (Exception ex)
            {
                // This catches exceptions other than WebException, such as the one
                // WebRequest.Create raises for a malformed Url.
                return new CheckStatusRunFailure
                {
                    actual = English.ERROR,
                    error = ex.ToString()
                };
            }

            return new CheckStatusSuccess
            {
                actual = statusCode.ToString()
            };
        }
    }
}
