/*
 * Keeps one report data adapter and dataset in static properties shared across the process.
 */
using System.Data.SqlClient;

using System.Data;

namespace FrameworkMVC.Relatorios.Repositorio
{
    public static class DatasetRelatorio
    {
        public static SqlDataAdapter DataAdapterRelatorio { get; set; }

        public static DataSet DsRelatorio { get; set; }

    }
}
