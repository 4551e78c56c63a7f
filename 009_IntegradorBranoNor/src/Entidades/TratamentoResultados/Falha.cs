using IntegradorBranoNor.Utilitarios.Enums;

namespace IntegradorBranoNor.Entidades.TratamentoResultados
{
    /// <summary>
    /// Representa uma falha registrada em um resultado.
    /// </summary>
    public class Falha
    {
        /// <summary>
        /// Inicializa uma nova instância da classe <see cref="Falha"/>.
        /// </summary>
        /// <param name="titulo">Título da falha.</param>
        /// <param name="mensagem">Mensagem descritiva da falha.</param>
        /// <param name="nivel">Nível da falha.</param>
        public Falha(string titulo, string mensagem, ENivelResultado nivel)
        {
            Titulo = titulo;
            Mensagem = mensagem;
            Nivel = nivel;
        }

        /// <summary>
        /// Obtém o título da falha.
        /// </summary>
        public string Titulo { get; }

        /// <summary>
        /// Obtém a mensagem descritiva da falha.
        /// </summary>
        public string Mensagem { get; }

        /// <summary>
        /// Obtém o nível da falha.
        /// </summary>
        public ENivelResultado Nivel { get; }
    }
}
