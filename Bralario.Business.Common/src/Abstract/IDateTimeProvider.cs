/*
 * Exposes local now, UTC now and today as DateTime properties behind an interface.
 */
using System;

namespace Bralario.Business.Common.Abstract
{
    public interface IDateTimeProvider
    {
        DateTime Now { get; }

        DateTime UtcNow { get; }
        DateTime Today { get; }
    }
}
