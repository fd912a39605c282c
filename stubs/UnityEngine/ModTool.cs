// Stand-in for ModTool's mod interface and the game's TeleportationArea: only what the mod's scripts use.
namespace ModTool.Interface
{
    public class ModBehaviour : UnityEngine.MonoBehaviour
    {
    }
}

public class TeleportationArea : UnityEngine.Behaviour
{
}
