namespace Bralario.Infrastructure.Concrete
{
	/// <summary>
	/// Criteria of the to-do list: the search text and paging of FilterCriteria, nothing more.
	/// </summary>
	public class ToDoCriteria : FilterCriteria
	{
	}
}
