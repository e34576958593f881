/*
 * Declares running an Action with a culture, given by its id, applied temporarily.
 */
using System;

namespace Bralario.Business.Common.Abstract
{
    public interface IThreadService
    {
        void TemporaryCulture(string cultureId, Action work);
    }
}
