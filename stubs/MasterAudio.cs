// Stands in for the MasterAudio plug-in's namespace: src/ imports DarkTonic.MasterAudio but calls
// nothing from it, so the namespace only needs one type to exist.
namespace DarkTonic.MasterAudio
{
    // Empty on purpose; nothing of MasterAudio is called.
    internal static class MasterAudioPlaceholder
    {
    }
}
