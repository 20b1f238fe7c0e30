/*
 * EF Core context with one set per stored entity. Each property calls Set<T>(), which hands back
 * the context's own set for that type, so one instance serves every repository in a request scope.
 * Querying Ads materialises Diaper and Toy objects, so one query returns both kinds with their
 * subtype fields.
 */
using Jalbevan.Domain.Entities;
using Microsoft.EntityFrameworkCore;

namespace Jalbevan.Infrastructure.Data;

public class JalbevanDbContext : DbContext
{
    public JalbevanDbContext(DbContextOptions<JalbevanDbContext> options) : base(options)
    {
    }

    public DbSet<Users> Users => Set<Users>();
    public DbSet<PasswordResetToken> PasswordResetTokens => Set<PasswordResetToken>();
    public DbSet<State> States => Set<State>();
    public DbSet<City> Cities => Set<City>();
    // Fraldas e brinquedos numa tabela só (TPH), com a mesma sequência de ids
    public DbSet<Ad> Ads => Set<Ad>();
    public DbSet<Diaper> Diapers => Set<Diaper>();
    public DbSet<Toy> Toys => Set<Toy>();
    public DbSet<BaseFile> BaseFiles => Set<BaseFile>();
}
