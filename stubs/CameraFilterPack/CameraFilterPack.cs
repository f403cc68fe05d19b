// Stand-in for the third-party camera filter asset: no image effect is drawn; Player only switches
// these components on and off.
using UnityEngine;

public class CameraFilterPack_TV_ARCADE : MonoBehaviour
{
}

public class CameraFilterPack_Color_RGB : MonoBehaviour
{
}
