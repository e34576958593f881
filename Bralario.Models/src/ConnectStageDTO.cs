/*
 * Transfer object naming one stage by id and name.
 */
namespace Bralario.Models
{
    public class ConnectStageDTO
    {
        public long Id { get; set; }
        public string Name { get; set; }
    }
}
