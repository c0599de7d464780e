// Stand-in for the S4 host program that loads the Filters plug-in; the host itself is not part of this project.
// The plug-in names this type in its model and uses none of its members.
namespace S4.Plugin.LineArrayMechanics
{
    public interface ILineArrayMechanics
    {
    }
}
