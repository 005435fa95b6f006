/*
 * Lists how a location is given: none, a variable, or text.
 */
namespace IXVEVO.ActiveCheckLocalMode.SharedObjects
{
    public enum LocationTypes
    {
        None,
        Variable,
        Text
    }
}
