/*
 * Computes a profit margin percentage from cost and a reduced sale price, choosing the formula by
 * two type codes, then clamping it to ±999.99 and rounding to two places.
 */
using System;

namespace FrameworkMVC.FuncoesRelatorio.Calculo
{
    public class Calculo
    {
        public static double CalculaMargemLucro(int tipoMargemLucro, int tipoPrecoVenda, double valorCusto, double valorVenda, double valorReducaoVenda)
        {
            double result = 0;
            double valorVendaNovo = valorVenda - valorReducaoVenda;

            if (tipoMargemLucro == 0)
            {
                // Margin over the reduced sale price: cost 60 and sale 100 give 100 - 6000/100 =
                // 40.
                if (tipoPrecoVenda == 0 && valorVendaNovo > 0)
                    result = 100 - (valorCusto * 100) / (valorVendaNovo);
                // Markup over cost: cost 60 and sale 100 give 4000/60 = 66.67.
                if (tipoPrecoVenda == 1 && valorCusto > 0)
                    result = ((valorVendaNovo - valorCusto) * 100) / valorCusto;
            }
            else
            {
                // The reduced profit is divided by the unreduced sale price.
                if (tipoMargemLucro == 1 && valorVenda > 0 && valorVendaNovo > 0)
                    result = Math.Round((((valorVendaNovo - valorCusto) / valorVenda) * 100),2);
            }
            // Other code combinations or non-positive divisors leave the result at zero.
            if (result < -999.99)
                result = -999.99;
            if (result > 999.99)
                result = 999.99;

            return Math.Round(result, 2);
        }
    }
}
