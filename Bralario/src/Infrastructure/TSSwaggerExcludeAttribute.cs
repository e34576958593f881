/*
 * Empty marker attribute that may be applied only to properties.
 */
using System;

namespace Bralario.Infrastructure
{
    [AttributeUsage(AttributeTargets.Property)]
    public class TSSwaggerExcludeAttribute: Attribute
    {
    }
}
