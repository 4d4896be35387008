// Plain stand-in of the head-look component that the zombie fetches and never calls.
using UnityEngine;

public class HeadLookController : MonoBehaviour
{
}
