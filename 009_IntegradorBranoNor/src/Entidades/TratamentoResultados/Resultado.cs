using IntegradorBranoNor.Contratos.TratamentoResultados;
using IntegradorBranoNor.Utilitarios.Enums;
using System.Collections.Generic;

namespace IntegradorBranoNor.Entidades.TratamentoResultados
{
    /// <summary>
    /// Resultado de uma operação: bem-sucedido até que uma falha seja adicionada.
    /// </summary>
    /// <typeparam name="T">Tipo do valor do resultado.</typeparam>
    public class Resultado<T> : IResultado<T>
    {
        private readonly List<Falha> _falhas = new List<Falha>();

        /// <inheritdoc/>
        public bool Sucesso => _falhas.Count == 0;

        /// <inheritdoc/>
        public T Valor { get; private set; }

        /// <inheritdoc/>
        public IReadOnlyList<Falha> Falhas => _falhas;

        /// <inheritdoc/>
        public void DefinirValor(T valor)
        {
            Valor = valor;
        }

        /// <inheritdoc/>
        public void AdicionarFalha(string titulo, string mensagem, ENivelResultado nivel)
        {
            _falhas.Add(new Falha(titulo, mensagem, nivel));
        }
    }
}
