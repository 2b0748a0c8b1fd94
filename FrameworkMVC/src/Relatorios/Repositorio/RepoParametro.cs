/*
 * Fetches report layout parameters from a web API into static state shared by all callers. Sessao
 * and Url must be set first; AtualizarFromWebApi then sends a GET carrying the session as a cookie
 * and deserializes the JSON reply into ParametroArquivo.
 */
using FrameworkMVC.Relatorios.Models;
using Newtonsoft.Json;
using System.IO;
using System.Net;
using System.Text;


namespace FrameworkMVC.Relatorios.Repositorio
{
    public static class RepoParametro
    {
        public static ParametrosLayoutRelatorio ParametroArquivo { get; set; }

        public static string Sessao { get; set; }
        public static string Url { get; set; }

        public static void AtualizarFromWebApi()
        {
            WebResponse response = null;

            // Url is joined by plain concatenation, so it must end with a slash.
            HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(Url + "api/WebApiRelatorio");
            webRequest.Method = "GET";
            webRequest.KeepAlive = true;
            webRequest.UserAgent = "Mozilla/5.0 (Windows NT 6.1; WOW64) AppleWebKit/537.36 (KHTML, like Gecko) Chrome/40.0.2214.111 Safari/537.36";
            webRequest.Accept = "text/html,application/xhtml+xml,application/xml;q=0.9,*/*;q=0.8";
            webRequest.ContentType = "application/json; charset=utf-8";
            webRequest.Headers.Add(HttpRequestHeader.Cookie, "ASP.NET_SessionId=" + Sessao);
            // GetResponse throws on a failed request or error status, leaving ParametroArquivo
            // unchanged.
            response = webRequest.GetResponse();

            if (response != null)
            {
                using Stream dataStream = response.GetResponseStream();
                using StreamReader reader = new StreamReader(dataStream, Encoding.UTF8);
                string responseFromServerJson = reader.ReadToEnd();
                // Overwrites the shared value seen by every caller.
                ParametroArquivo = JsonConvert.DeserializeObject<ParametrosLayoutRelatorio>(responseFromServerJson);
            }


        }




    }
}
