/*
 * Callbacks a documentation part receives on area or duration changes, plus a check before
 * sending.
 */
using System;

namespace Pflanzenbau
{
    public interface IDocumentationComponent
    {
        void AreaChanged(double newArea);

        void DurationChanged(TimeSpan duration);

        bool ValidateForSending();
    }
}
