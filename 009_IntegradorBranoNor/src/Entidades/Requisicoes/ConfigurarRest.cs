using Newtonsoft.Json;
using RestSharp;

namespace IntegradorBranoNor.Entidades.Requisicoes
{
    /// <summary>
    /// Monta uma requisição RestSharp passo a passo.
    /// </summary>
    public class ConfigurarRest
    {
        private readonly RestRequest _requisicao;

        /// <summary>
        /// Inicializa uma nova instância da classe <see cref="ConfigurarRest"/>.
        /// </summary>
        /// <param name="url">Caminho do recurso, relativo ao endereço base da API.</param>
        /// <param name="metodo">Método HTTP da requisição.</param>
        public ConfigurarRest(string url, Method metodo)
        {
            _requisicao = new RestRequest(url, metodo);
        }

        /// <summary>
        /// Adiciona o objeto informado, serializado em JSON, à requisição.
        /// </summary>
        /// <param name="objeto">Objeto a ser serializado.</param>
        /// <param name="tipoParametro">Tipo do parâmetro, em geral <see cref="ParameterType.RequestBody"/>.</param>
        /// <returns>A própria configuração, para encadear chamadas.</returns>
        public ConfigurarRest AdicionarCorpoJson(object objeto, ParameterType tipoParametro)
        {
            _requisicao.AddParameter("application/json", JsonConvert.SerializeObject(objeto), "application/json", tipoParametro);
            return this;
        }

        /// <summary>
        /// Devolve a requisição configurada.
        /// </summary>
        /// <returns>Requisição pronta para execução.</returns>
        public IRestRequest Construir()
        {
            return _requisicao;
        }
    }
}
