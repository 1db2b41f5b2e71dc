// Stand-in for the enums of System.Devices (the desktop library that reaches a Windows CE terminal
// over ActiveSync), with only the members PocketSetup uses.
namespace System.Devices
{
    public enum SpecialFolder
    {
        Startup
    }

    public enum ProcessCreationFlags
    {
        None = 0
    }
}
