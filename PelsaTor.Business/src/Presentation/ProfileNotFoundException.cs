/*
 * Sealed exception that only passes a caller-supplied message to Exception.
 */
using System;

namespace PelsaTor.Presentation
{
    public sealed class ProfileNotFoundException : Exception
    {
        public ProfileNotFoundException(string message) : base(message) { }
    }
}
