// Stand-in for the external Embbeding API server that part 009 (ServicoEmbbeding.GerarLinkMagico)
// calls. It is not that server: it listens on 127.0.0.1, takes the POST at the endpoint's path,
// computes a magic link from the userEmail and reportId it gets, and answers in the reply shape
// that RespostaEmbbeding reads (success, result, targetUrl, error{code, message, details}).
// A missing field or a body that is not JSON gets an error reply; any other path gets a plain
// text 404.
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;

namespace Stubs
{
    public sealed class EmbeddingApiStub : IDisposable
    {
        public const string Caminho = "/api/embbeding/link-magico";

        private readonly HttpListener _ouvinte = new HttpListener();
        private int _requisicoes;

        private EmbeddingApiStub(int porta)
        {
            Endereco = $"http://127.0.0.1:{porta}/";
            _ouvinte.Prefixes.Add(Endereco);
            _ouvinte.Start();
            Task.Run(Atender);
        }

        /// <summary>Base address, e.g. "http://127.0.0.1:5080/".</summary>
        public string Endereco { get; }

        /// <summary>Requests received at the endpoint's path.</summary>
        public int RequisicoesRecebidas => Volatile.Read(ref _requisicoes);

        /// <summary>Starts listening on 127.0.0.1 at the given port, or at a free one when it is 0.</summary>
        public static EmbeddingApiStub Iniciar(int porta = 0)
        {
            if (porta == 0)
            {
                var livre = new TcpListener(IPAddress.Loopback, 0);
                livre.Start();
                porta = ((IPEndPoint)livre.LocalEndpoint).Port;
                livre.Stop();
            }
            return new EmbeddingApiStub(porta);
        }

        private async Task Atender()
        {
            while (_ouvinte.IsListening)
            {
                HttpListenerContext contexto;
                try { contexto = await _ouvinte.GetContextAsync(); }
                catch (Exception) { return; }
                try { Responder(contexto); }
                catch (Exception) { contexto.Response.Abort(); }
            }
        }

        private void Responder(HttpListenerContext contexto)
        {
            var pedido = contexto.Request;
            if (pedido.HttpMethod != "POST" || pedido.Url.AbsolutePath.TrimEnd('/') != Caminho)
            {
                Enviar(contexto.Response, 404, "text/plain", "Not found");
                return;
            }
            Interlocked.Increment(ref _requisicoes);

            string corpo;
            using (var leitor = new System.IO.StreamReader(pedido.InputStream, Encoding.UTF8))
                corpo = leitor.ReadToEnd();

            JsonObject dados;
            try { dados = JsonNode.Parse(corpo) as JsonObject; }
            catch (JsonException) { dados = null; }
            if (dados == null)
            {
                Enviar(contexto.Response, 400, "application/json", Erro("body is not a JSON object"));
                return;
            }

            string email = Texto(dados, "userEmail");
            string relatorio = Texto(dados, "reportId");
            var faltando = new StringBuilder();
            if (email == null) faltando.Append("userEmail missing");
            if (relatorio == null) faltando.Append(faltando.Length > 0 ? ", " : "").Append("reportId missing");
            if (faltando.Length > 0)
            {
                Enviar(contexto.Response, 400, "application/json", Erro(faltando.ToString()));
                return;
            }

            // The link opens the report for that user, with a fresh random token for each link.
            string caminhoRelatorio = "/embed/report/" + Uri.EscapeDataString(relatorio);
            string token = Convert.ToHexString(Guid.NewGuid().ToByteArray()).ToLowerInvariant();
            string link = Endereco.TrimEnd('/') + caminhoRelatorio
                + "?user=" + Uri.EscapeDataString(email) + "&token=" + token;
            var resposta = new JsonObject
            {
                ["success"] = true,
                ["result"] = link,
                ["targetUrl"] = caminhoRelatorio,
                ["error"] = null,
                ["unAuthorizedRequest"] = false,
                ["__abp"] = true
            };
            Enviar(contexto.Response, 200, "application/json", resposta.ToJsonString());
        }

        private static string Texto(JsonObject dados, string nome)
        {
            string valor = dados[nome] is JsonValue v && v.TryGetValue(out string s) ? s.Trim() : null;
            return string.IsNullOrEmpty(valor) ? null : valor;
        }

        private static string Erro(string detalhes)
        {
            return new JsonObject
            {
                ["success"] = false,
                ["result"] = null,
                ["targetUrl"] = null,
                ["error"] = new JsonObject { ["code"] = 400, ["message"] = "Invalid", ["details"] = detalhes },
                ["unAuthorizedRequest"] = false,
                ["__abp"] = true
            }.ToJsonString();
        }

        private static void Enviar(HttpListenerResponse resposta, int status, string tipo, string texto)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(texto);
            resposta.StatusCode = status;
            resposta.ContentType = tipo + "; charset=utf-8";
            resposta.ContentLength64 = bytes.Length;
            resposta.OutputStream.Write(bytes, 0, bytes.Length);
            resposta.Close();
        }

        public void Dispose()
        {
            _ouvinte.Close();
        }
    }
}
