using Bralario.Infrastructure.Abstract;

namespace Bralario.Data.Abstract
{
	/// <summary>
	/// A repository of T entities over a TContext data context (EfRepository&lt;TContext, T&gt;);
	/// the repository interfaces built on it declare their own members.
	/// </summary>
	public interface IRepository<TContext, T> where TContext : IDbContext where T : class
	{
	}
}
