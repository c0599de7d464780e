// Stand-in for the S4 host program that loads the Filters plug-in; the host itself is not part of this project.
// The plug-in's controllers import this namespace and use no type of it; a namespace reaches
// another assembly only through a type, so it holds the host's plug-in contract, empty.
namespace S4.Plugin.Interfaces
{
    public interface IPlugin
    {
    }
}
