/*
 * Declares a class with no members except an explicit parameterless constructor.
 */
namespace Bralario.Models
{
  public class SubscriptionTemplateEntry
  {
    public SubscriptionTemplateEntry() { }
  }
}
