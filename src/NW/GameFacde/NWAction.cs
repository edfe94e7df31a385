/*
 * Callback delegate types taking either no argument or one argument.
 */
namespace NW.GameFacde
{
    public delegate void NWAction();

    public delegate void NWAction<in T>(T arg);
}
