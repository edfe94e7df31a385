/*
 * Delegate type for handlers that take an EventArgs notice and return nothing.
 */
using System;
namespace PELDENOR
{
    public delegate void EventAction(EventArgs notice);
}
