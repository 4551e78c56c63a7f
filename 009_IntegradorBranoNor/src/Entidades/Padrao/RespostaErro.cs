using Newtonsoft.Json;

namespace IntegradorBranoNor.Entidades.Padrao
{
    /// <summary>
    /// Representa as informações de erro devolvidas pela API Embbeding no campo "error".
    /// </summary>
    public class RespostaErro
    {
        /// <summary>
        /// Obtém ou define o código do erro.
        /// </summary>
        [JsonProperty("code")]
        public int Codigo { get; set; }

        /// <summary>
        /// Obtém ou define a mensagem do erro.
        /// </summary>
        [JsonProperty("message")]
        public string Mensagem { get; set; }

        /// <summary>
        /// Obtém ou define os detalhes do erro.
        /// </summary>
        [JsonProperty("details")]
        public string Detalhes { get; set; }
    }
}
