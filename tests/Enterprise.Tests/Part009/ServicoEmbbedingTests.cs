using IntegradorBranoNor.Contratos.TratamentoResultados;
using IntegradorBranoNor.Dto.Padrao;
using IntegradorBranoNor.Entidades.Padrao;
using IntegradorBranoNor.Servicos.Padrao;
using IntegradorBranoNor.Servicos.Requisicoes;
using IntegradorBranoNor.Utilitarios.Enums;
using Stubs;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

namespace Enterprise.Tests.Part009
{
    public class ServicoEmbbedingTests
    {
        private static Task<IResultado<RespostaEmbbeding>> Gerar(string urlBase, DtoEmbbeding dto, CancellationToken token = default)
        {
            return new ServicoEmbbeding(new ApiRest(urlBase)).GerarLinkMagico(dto, token);
        }

        private static DtoEmbbeding Dto(string email = "ana@example.com", string relatorio = "vendas-2024")
        {
            return new DtoEmbbeding { EmailUsuario = email, IdRelatorio = relatorio };
        }

        [Fact]
        public async Task GerarLinkMagicoReturnsTheLinkTheApiComputed()
        {
            using var api = EmbeddingApiStub.Iniciar();

            var resultado = await Gerar(api.Endereco, Dto());

            Assert.True(resultado.Sucesso);
            Assert.Empty(resultado.Falhas);
            Assert.StartsWith(api.Endereco + "embed/report/vendas-2024?user=ana%40example.com&token=", resultado.Valor.Resultado);
            Assert.Equal("/embed/report/vendas-2024", resultado.Valor.UrlDestino);
        }

        [Fact]
        public async Task ApiErrorReplyBecomesAFailureTitledWithItsCode()
        {
            using var api = EmbeddingApiStub.Iniciar();

            // Blank passes the local check (not empty) but the API reads it as missing.
            var resultado = await Gerar(api.Endereco, Dto(email: "   "));

            Assert.False(resultado.Sucesso);
            Assert.Null(resultado.Valor);
            var falha = Assert.Single(resultado.Falhas);
            Assert.Equal("400", falha.Titulo);
            Assert.Equal("Invalid: userEmail missing", falha.Mensagem);
            Assert.Equal(ENivelResultado.Erro, falha.Nivel);
        }

        [Fact]
        public async Task FailedValidationSendsNoRequest()
        {
            using var api = EmbeddingApiStub.Iniciar();

            var resultado = await Gerar(api.Endereco, Dto(email: "", relatorio: null));

            Assert.False(resultado.Sucesso);
            Assert.Equal(2, resultado.Falhas.Count);
            Assert.All(resultado.Falhas, f => Assert.Equal(ENivelResultado.Erro, f.Nivel));
            Assert.Equal(0, api.RequisicoesRecebidas);
        }

        [Fact]
        public async Task CancelledCallIsRecordedAsInformation()
        {
            using var api = EmbeddingApiStub.Iniciar();

            var resultado = await Gerar(api.Endereco, Dto(), new CancellationToken(true));

            Assert.False(resultado.Sucesso);
            var falha = Assert.Single(resultado.Falhas);
            Assert.Equal("Operação Cancelada", falha.Titulo);
            Assert.Equal(ENivelResultado.Informacao, falha.Nivel);
        }

        [Fact]
        public async Task ReplyBodyThatIsNotJsonIsASerializationError()
        {
            using var api = EmbeddingApiStub.Iniciar();

            // A base address with a wrong path reaches a plain text "Not found" page.
            var resultado = await Gerar(api.Endereco + "outro/", Dto());

            var falha = Assert.Single(resultado.Falhas);
            Assert.Equal("Erro de Serialização", falha.Titulo);
            Assert.Equal(ENivelResultado.Erro, falha.Nivel);
        }

        [Fact]
        public async Task UnreachableApiIsARequestError()
        {
            string endereco;
            using (var api = EmbeddingApiStub.Iniciar())
                endereco = api.Endereco;

            var resultado = await Gerar(endereco, Dto());

            var falha = Assert.Single(resultado.Falhas);
            Assert.Equal("Erro na Requisição", falha.Titulo);
            Assert.Contains(endereco + "api/embbeding/link-magico", falha.Mensagem);
        }
    }
}
