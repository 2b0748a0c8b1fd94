/*
 * Checks the profit margin function against fixed cases of margin type, sale price type, cost,
 * sale and reduction.
 */
using FrameworkMVC.FuncoesRelatorio.Calculo;
using Xunit;

namespace FrameworkMVC.Testes
{
    public class CalculoTestes
    {
        [Theory]
        [InlineData(0, 0, 60, 100, 0, 40)]
        [InlineData(0, 1, 60, 100, 0, 66.67)]
        [InlineData(1, 0, 60, 100, 20, 20)]
        [InlineData(0, 0, 60, 100, 100, 0)]
        [InlineData(1, 0, 60, 100, 150, 0)]
        [InlineData(0, 1, 0.01, 100, 0, 999.99)]
        [InlineData(0, 0, 100000, 1, 0, -999.99)]
        public void CalculaMargemLucro(int tipoMargemLucro, int tipoPrecoVenda, double custo, double venda, double reducao, double esperado)
        {
            // Doubles are compared exactly, so results must come back already rounded, as 66.67
            // shows.
            Assert.Equal(esperado, Calculo.CalculaMargemLucro(tipoMargemLucro, tipoPrecoVenda, custo, venda, reducao));
        }
    }
}
