/*
 * Declares Spokes as an empty public class with no members.
 */
namespace Plantronics.UC.SpokesWrapper
{
    public class Spokes
    {
    }
}
