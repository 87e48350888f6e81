using System.Data.Entity;
using Npgsql;

namespace QuabeNia.QuizEngine
{
    /// <summary>
    /// Registers the PostgreSQL provider under "Npgsql". EF finds this class in the context's assembly.
    /// </summary>
    public class QuizDbConfiguration : DbConfiguration
    {
        public QuizDbConfiguration()
        {
            SetProviderFactory("Npgsql", NpgsqlFactory.Instance);
            SetProviderServices("Npgsql", NpgsqlServices.Instance);
            // The schema comes from schema.sql, so EF neither creates nor checks the database.
            SetDatabaseInitializer<QuizContext>(null);
        }
    }
}
