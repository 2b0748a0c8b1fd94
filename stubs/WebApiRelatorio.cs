// Stand-in for the web application's api/WebApiRelatorio: for the session in the cookie ASP.NET_SessionId it
// answers the file <sessao>.json of a folder, the report parameters kept for it, and 404 where there is none.
using System.IO;
using System.Net;
using System.Threading.Tasks;

namespace FrameworkMVC.Stubs
{
    public static class WebApiRelatorio
    {
        public static void Iniciar(string pasta, int porta)
        {
            var listener = new HttpListener();
            listener.Prefixes.Add($"http://127.0.0.1:{porta}/");
            listener.Start();
            Task.Run(async () =>
            {
                while (true)
                {
                    var contexto = await listener.GetContextAsync();
                    var arquivo = Path.Combine(pasta, contexto.Request.Cookies["ASP.NET_SessionId"]?.Value + ".json");
                    if (contexto.Request.Url.AbsolutePath != "/api/WebApiRelatorio" || !File.Exists(arquivo))
                        contexto.Response.StatusCode = 404;
                    else
                    {
                        contexto.Response.ContentType = "application/json; charset=utf-8";
                        contexto.Response.OutputStream.Write(File.ReadAllBytes(arquivo));
                    }
                    contexto.Response.Close();
                }
            });
        }
    }
}
