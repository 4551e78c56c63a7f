using IntegradorBranoNor.Contratos.Requisicoes;
using IntegradorBranoNor.Excecoes;
using RestSharp;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace IntegradorBranoNor.Servicos.Requisicoes
{
    /// <summary>
    /// Executa requisições REST com RestSharp contra o endereço base da API.
    /// </summary>
    public class ApiRest : IApiRest
    {
        private readonly RestClient _cliente;

        /// <summary>
        /// Inicializa uma nova instância da classe <see cref="ApiRest"/>.
        /// </summary>
        /// <param name="urlBase">Endereço base da API, por exemplo "http://127.0.0.1:5080/".</param>
        /// <exception cref="ArgumentNullException">Lançado quando <paramref name="urlBase"/> é nulo.</exception>
        public ApiRest(string urlBase)
        {
            _cliente = new RestClient(urlBase ?? throw new ArgumentNullException(nameof(urlBase)));
        }

        /// <inheritdoc/>
        public async Task<IRestResponse> ExecutarRequisicaoAsync(IRestRequest requisicao, CancellationToken tokenCancelamento)
        {
            IRestResponse resposta;
            try
            {
                resposta = await _cliente.ExecuteAsync(requisicao, tokenCancelamento);
            }
            catch (OperationCanceledException)
            {
                throw;
            }
            catch (Exception ex) when (tokenCancelamento.IsCancellationRequested)
            {
                // Com o token já cancelado, o RestSharp pode falhar ao abortar uma requisição
                // que ainda não começou; isso continua sendo um cancelamento.
                throw new OperationCanceledException(ex.Message, ex, tokenCancelamento);
            }
            catch (Exception ex)
            {
                throw new ExcecaoRequisicaoApi(DescreverFalha(requisicao, ex.Message), ex);
            }

            // Uma resposta interrompida pelo cancelamento não é falha de comunicação.
            tokenCancelamento.ThrowIfCancellationRequested();

            // Uma resposta HTTP de erro (4xx, 5xx) é devolvida ao chamador, que lê o corpo;
            // só a falta de resposta (conexão recusada, tempo esgotado) é tratada como falha.
            if (resposta.ResponseStatus != ResponseStatus.Completed)
            {
                throw new ExcecaoRequisicaoApi(
                    DescreverFalha(requisicao, $"{resposta.ResponseStatus}: {resposta.ErrorMessage}"),
                    resposta.ErrorException);
            }

            return resposta;
        }

        private string DescreverFalha(IRestRequest requisicao, string motivo)
        {
            return $"{requisicao.Method} {_cliente.BuildUri(requisicao)} falhou: {motivo}";
        }
    }
}
