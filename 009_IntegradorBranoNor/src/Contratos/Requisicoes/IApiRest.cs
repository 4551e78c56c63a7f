using RestSharp;
using System.Threading;
using System.Threading.Tasks;

namespace IntegradorBranoNor.Contratos.Requisicoes
{
    /// <summary>
    /// Interface para execução de requisições REST contra a API.
    /// </summary>
    public interface IApiRest
    {
        /// <summary>
        /// Executa a requisição informada e devolve a resposta da API.
        /// </summary>
        /// <param name="requisicao">Requisição a ser executada.</param>
        /// <param name="tokenCancelamento">Token de cancelamento da operação.</param>
        /// <returns>Resposta da requisição REST.</returns>
        /// <exception cref="Excecoes.ExcecaoRequisicaoApi">Lançada quando a requisição não chega a obter resposta.</exception>
        /// <exception cref="System.OperationCanceledException">Lançada quando a operação é cancelada.</exception>
        Task<IRestResponse> ExecutarRequisicaoAsync(IRestRequest requisicao, CancellationToken tokenCancelamento);
    }
}
