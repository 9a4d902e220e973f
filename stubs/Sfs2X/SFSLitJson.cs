// Stands in for SFSLitJson, the JSON library shipped with the SmartFoxServer 2X client API. The game
// imports its namespace (RankModule) without using a type from it, so it only has to exist.
namespace SFSLitJson
{
    internal static class NamespaceMarker { }
}
