/*
 * Pairs an id with a date held as an int. The class defines no encoding for that int.
 */
using Bralario.Infrastructure;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Bralario.Models
{
    public class SampleIntDate
    {
        public long Id { get; set; }
        public int DateAsInt { get; set; }
    }
}
