using UnityEngine;

public class Styles : MonoBehaviour
{
}
