using Newtonsoft.Json;

namespace IntegradorBranoNor.Entidades.Padrao
{
    /// <summary>
    /// Representa a resposta da API Embbeding contendo informações sobre o sucesso da operação,
    /// erros, URLs e outros metadados relacionados à requisição.
    /// </summary>
    public class RespostaEmbbeding
    {
        #region Propriedades de Status

        /// <summary>
        /// Obtém ou define um valor que indica se a requisição do cliente para a API foi bem-sucedida.
        /// </summary>
        [JsonProperty("success")]
        public bool Sucesso { get; set; }

        /// <summary>
        /// Obtém ou define um valor que indica se a requisição não foi autorizada.
        /// </summary>
        [JsonProperty("unAuthorizedRequest")]
        public bool SolicitacaoNaoAutorizada { get; set; }

        /// <summary>
        /// Obtém ou define o valor do campo "__abp" da resposta.
        /// </summary>
        [JsonProperty("__abp")]
        public bool Abp { get; set; }
        #endregion

        #region Propriedades de Resultado e Erro

        /// <summary>
        /// Obtém ou define informações adicionais sobre o erro, caso o campo "error" não seja nulo.
        /// </summary>
        [JsonProperty("error")]
        public RespostaErro Erro { get; set; }

        /// <summary>
        /// Mapped as a plain string, so a JSON object or array in "result" makes deserialization
        /// fail and is reported as a serialization error. A missing or null "result" leaves this
        /// null, even when "success" is true.
        /// </summary>
        [JsonProperty("result")]
        public string Resultado { get; set; }
        #endregion

        #region Propriedades de URL

        /// <summary>
        /// Obtém ou define o caminho da URL na requisição.
        /// </summary>
        [JsonProperty("targetUrl")]
        public string UrlDestino { get; set; }
        #endregion
    }
}
