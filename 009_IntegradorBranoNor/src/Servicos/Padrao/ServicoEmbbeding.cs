/*
 * Generates a magic link through a single POST call. GerarLinkMagico first validates the DTO into
 * a fresh result, then builds a request whose JSON body is the DTO and sends it through the
 * injected IApiRest. TratarRetornoApi then deserializes the response content and either stores it
 * as the result value or records a failure. Exceptions raised while building, sending or reading
 * the request become failures on the returned result instead of reaching the caller.
 */
using IntegradorBranoNor.Contratos.Padrao;
using IntegradorBranoNor.Contratos.Requisicoes;
using IntegradorBranoNor.Contratos.TratamentoResultados;
using IntegradorBranoNor.Dto.Padrao;
using IntegradorBranoNor.Entidades.Padrao;
using IntegradorBranoNor.Entidades.Requisicoes;
using IntegradorBranoNor.Entidades.TratamentoResultados;
using IntegradorBranoNor.Excecoes;
using IntegradorBranoNor.Utilitarios;
using IntegradorBranoNor.Utilitarios.Enums;
using Newtonsoft.Json;
using RestSharp;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace IntegradorBranoNor.Servicos.Padrao
{
    /// <summary>
    /// Serviço para geração de link mágico utilizando a API Embbeding.
    /// </summary>
    public class ServicoEmbbeding : IServicoEmbbeding
    {
        /// <summary>
        /// Required dependency; the constructor rejects null, so later calls can use it without
        /// checks.
        /// </summary>
        private readonly IApiRest _apiRest;

        /// <summary>
        /// Inicializa uma nova instância da classe <see cref="ServicoEmbbeding"/>.
        /// </summary>
        /// <param name="apiRest">Instância do serviço de requisições REST.</param>
        /// <exception cref="ArgumentNullException">Lançado quando <paramref name="apiRest"/> é nulo.</exception>
        public ServicoEmbbeding(IApiRest apiRest)
        {
            _apiRest = apiRest ?? throw new ArgumentNullException(nameof(apiRest));
        }

        /// <inheritdoc/>
        public async Task<IResultado<RespostaEmbbeding>> GerarLinkMagico(DtoEmbbeding dtoEmbbeding, CancellationToken tokenCancelamento = default)
        {
            var resultado = new Resultado<RespostaEmbbeding>();

            dtoEmbbeding.Validar(resultado);
            // A validation failure returns before any request is built, so invalid input never
            // reaches the API.
            if (!resultado.Sucesso) return resultado;

            try
            {
                var requestRest = GerarConfiguracaoRestSharp(dtoEmbbeding);
                var respostaApi = await _apiRest.ExecutarRequisicaoAsync(requestRest, tokenCancelamento);

                // Fills the same result instance that is returned below, so its value or failures
                // come from the API response.
                TratarRetornoApi(respostaApi, resultado);
            }
            catch (OperationCanceledException)
            {
                // Cancellation is caught before the general Exception handler and is recorded at
                // Informacao level, so it is not reported as an unexpected error.
                resultado.AdicionarFalha(
                    "Operação Cancelada",
                    "A operação foi cancelada pelo usuário.",
                    ENivelResultado.Informacao);
            }
            catch (ExcecaoRequisicaoApi ex)
            {
                // Caught before Exception so the detailed message from the request exception is
                // kept.
                resultado.AdicionarFalha(
                    "Erro na Requisição",
                    ex.MensagemDetalhada,
                    ENivelResultado.Erro);
            }
            catch (Exception ex)
            {
                resultado.AdicionarFalha(
                    "Erro Inesperado",
                    $"Falha ao processar a requisição: {ex.Message}",
                    ENivelResultado.Erro);
            }

            return resultado;
        }

        /// <summary>
        /// Gera a configuração RestSharp para o DTO de embbeding.
        /// </summary>
        /// <param name="dtoEmbbeding">DTO contendo os dados de embbeding.</param>
        /// <returns>Configuração RestSharp para execução da requisição.</returns>
        private IRestRequest GerarConfiguracaoRestSharp(DtoEmbbeding dtoEmbbeding)
        {
            // If the endpoint has no description, the null is replaced with an empty string rather
            // than passed to ConfigurarRest.
            var urlRequisicao = ValidacoesComuns.ObterDescricao(EEndpoint.GerarLinkMagico) ?? "";

            var configuracaoRest = new ConfigurarRest(urlRequisicao, Method.POST)
                .AdicionarCorpoJson(dtoEmbbeding,ParameterType.RequestBody);
            return configuracaoRest.Construir();
        }

        /// <summary>
        /// Processa a resposta da API e preenche o resultado.
        /// </summary>
        /// <param name="respostaApi">Resposta da requisição REST.</param>
        /// <param name="resultado">Resultado a ser preenchido com os dados processados.</param>
        private void TratarRetornoApi(IRestResponse respostaApi, IResultado<RespostaEmbbeding> resultado)
        {
            try
            {
                var retorno = JsonConvert.DeserializeObject<RespostaEmbbeding>(respostaApi.Content);
                // Sucesso decides first, so the value is set even if an error object is also
                // present. Otherwise the error code becomes the failure title and the text is
                // "Mensagem: Detalhes"; for example, Mensagem "A" with Detalhes "B" gives "A: B".
                if (retorno.Sucesso)
                {
                    resultado.DefinirValor(retorno);
                }
                else if (retorno.Erro != null)
                {
                    resultado.AdicionarFalha(
                        retorno.Erro.Codigo.ToString(),
                        $"{retorno.Erro.Mensagem}: {retorno.Erro.Detalhes}",
                        ENivelResultado.Erro);
                }
                else
                {
                    resultado.AdicionarFalha(
                        "Erro Desconhecido",
                        "A API retornou falha sem detalhes específicos.",
                        ENivelResultado.Erro);
                }
            }
            catch (JsonException ex)
            {
                // Only JSON parsing errors are handled here; any other exception goes up to
                // GerarLinkMagico and is recorded as "Erro Inesperado".
                resultado.AdicionarFalha(
                    "Erro de Serialização",
                    $"Falha ao deserializar a resposta: {ex.Message}",
                    ENivelResultado.Erro);
            }
        }
    }
}
