using System;

namespace IntegradorBranoNor.Excecoes
{
    /// <summary>
    /// Exceção lançada quando uma requisição à API não obtém resposta.
    /// </summary>
    public class ExcecaoRequisicaoApi : Exception
    {
        /// <summary>
        /// Obtém a descrição detalhada da falha, com o método, o endereço e o motivo.
        /// </summary>
        public string MensagemDetalhada { get; }

        /// <summary>
        /// Inicializa uma nova instância da classe <see cref="ExcecaoRequisicaoApi"/>.
        /// </summary>
        /// <param name="mensagemDetalhada">Descrição detalhada da falha.</param>
        /// <param name="excecaoInterna">Exceção que causou a falha, se houver.</param>
        public ExcecaoRequisicaoApi(string mensagemDetalhada, Exception excecaoInterna)
            : base("Falha na requisição à API.", excecaoInterna)
        {
            MensagemDetalhada = mensagemDetalhada;
        }
    }
}
