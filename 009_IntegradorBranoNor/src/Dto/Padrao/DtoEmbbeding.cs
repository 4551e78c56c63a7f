using IntegradorBranoNor.Contratos.TratamentoResultados;
using IntegradorBranoNor.Entidades.Padrao;
using IntegradorBranoNor.Utilitarios.Enums;
using Newtonsoft.Json;

namespace IntegradorBranoNor.Dto.Padrao
{
    /// <summary>
    /// Parâmetros enviados à API Embbeding para gerar o link mágico de um relatório.
    /// </summary>
    public class DtoEmbbeding
    {
        /// <summary>
        /// Obtém ou define o e-mail do usuário que acessará o relatório pelo link.
        /// </summary>
        [JsonProperty("userEmail")]
        public string EmailUsuario { get; set; }

        /// <summary>
        /// Obtém ou define o identificador do relatório.
        /// </summary>
        [JsonProperty("reportId")]
        public string IdRelatorio { get; set; }

        /// <summary>
        /// Valida os parâmetros, adicionando ao resultado uma falha para cada campo obrigatório não informado.
        /// </summary>
        /// <param name="resultado">Resultado que recebe as falhas de validação.</param>
        public void Validar(IResultado<RespostaEmbbeding> resultado)
        {
            if (string.IsNullOrEmpty(EmailUsuario))
                resultado.AdicionarFalha("Validação", "O e-mail do usuário é obrigatório.", ENivelResultado.Erro);

            if (string.IsNullOrEmpty(IdRelatorio))
                resultado.AdicionarFalha("Validação", "O identificador do relatório é obrigatório.", ENivelResultado.Erro);
        }
    }
}
