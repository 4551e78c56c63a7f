// Command line start of the stand-in for the external Embbeding API server (see EmbeddingApiStub.cs).
// dotnet run --project stubs/EmbeddingApiStub -- [port]   (default 5080; Ctrl+C stops it)
using System;
using System.Threading;

namespace Stubs
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            int porta = args.Length > 0 ? int.Parse(args[0]) : 5080;
            using var stub = EmbeddingApiStub.Iniciar(porta);
            var parar = new ManualResetEventSlim();
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; parar.Set(); };
            Console.WriteLine($"Embbeding API stand-in listening on {stub.Endereco} (POST {EmbeddingApiStub.Caminho})");
            parar.Wait();
        }
    }
}
