using System;

namespace Bralario.Infrastructure
{
    /// <summary>
    /// Turns a UTC time into the local time of whoever implements it.
    /// </summary>
    public interface ILocalDateTimeConverter
    {
        DateTime ToLocalTime(DateTime dateTime);
    }
}
