using IntegradorBranoNor.Entidades.TratamentoResultados;
using IntegradorBranoNor.Utilitarios.Enums;
using System.Collections.Generic;

namespace IntegradorBranoNor.Contratos.TratamentoResultados
{
    /// <summary>
    /// Interface para o resultado de uma operação: o valor obtido ou as falhas ocorridas.
    /// </summary>
    /// <typeparam name="T">Tipo do valor do resultado.</typeparam>
    public interface IResultado<T>
    {
        /// <summary>
        /// Obtém um valor que indica se a operação foi bem-sucedida, isto é, se nenhuma falha foi adicionada.
        /// </summary>
        bool Sucesso { get; }

        /// <summary>
        /// Obtém o valor do resultado.
        /// </summary>
        T Valor { get; }

        /// <summary>
        /// Obtém as falhas adicionadas ao resultado, na ordem em que ocorreram.
        /// </summary>
        IReadOnlyList<Falha> Falhas { get; }

        /// <summary>
        /// Define o valor do resultado.
        /// </summary>
        /// <param name="valor">Valor obtido pela operação.</param>
        void DefinirValor(T valor);

        /// <summary>
        /// Adiciona uma falha ao resultado, que deixa de ser bem-sucedido.
        /// </summary>
        /// <param name="titulo">Título da falha.</param>
        /// <param name="mensagem">Mensagem descritiva da falha.</param>
        /// <param name="nivel">Nível da falha.</param>
        void AdicionarFalha(string titulo, string mensagem, ENivelResultado nivel);
    }
}
