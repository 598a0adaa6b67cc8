/*
 * Declares an empty public class with no members or behavior.
 */
using StandalonePreqrequisiteScreen.Properties;

namespace dordaNix
{
    public class ExportedResources { }
}
