using IntegradorBranoNor.Contratos.TratamentoResultados;
using IntegradorBranoNor.Dto.Padrao;
using IntegradorBranoNor.Entidades.Padrao;
using System.Threading;
using System.Threading.Tasks;

namespace IntegradorBranoNor.Contratos.Padrao
{
    /// <summary>
    /// Interface para serviço de geração de link mágico através da API Embbeding.
    /// </summary>
    public interface IServicoEmbbeding
    {
        /// <summary>
        /// Gera um link mágico para acesso a relatórios da plataforma Count através da API Embbeding.
        /// </summary>
        /// <param name="dtoEmbbeding">DTO contendo os parâmetros necessários para geração do link.</param>
        /// <param name="tokenCancelamento">Token de cancelamento da operação.</param>
        /// <returns>Resultado contendo a resposta da API com informações do link gerado.</returns>
        Task<IResultado<RespostaEmbbeding>> GerarLinkMagico(DtoEmbbeding dtoEmbbeding, CancellationToken tokenCancelamento = default);
    }
}
