/*
 * Entity Framework context over the DefaultConnection database for client type and user total
 * statistics.
 */
using Bralario.Models.Statistics;
using System.Data.Entity;

namespace Bralario.Data.Concrete
{
    public class StatisticsContext : DbContext
    {
        public StatisticsContext() : base("DefaultConnection")
        {
        }

        public DbSet<ClientType> ClientTypes { get; set; }

        public DbSet<UserTotal> UserTotals { get; set; }

        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            // Maps both sets into the Statistics schema instead of the database's default schema.
            modelBuilder.HasDefaultSchema("Statistics");
            base.OnModelCreating(modelBuilder);
        }
    }
}
