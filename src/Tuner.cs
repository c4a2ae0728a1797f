using UnityEngine;

/// <summary>
/// GameMgr's tuning component; GameMgr holds it but reads nothing from it.
/// </summary>
public class Tuner : MonoBehaviour
{
}
