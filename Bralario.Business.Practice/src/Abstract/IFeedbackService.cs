/*
 * Declares a single method that accepts a Feedback object and returns nothing.
 */
using Bralario.Business.Practice.Models;

namespace Bralario.Business.Practice.Abstract
{
    public interface IFeedbackService
    {
        void Create(Feedback userFeedback);
    }
}
