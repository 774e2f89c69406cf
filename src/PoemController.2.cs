using TMPro;
using UnityEngine;

public partial class PoemController : MonoBehaviour
{
}
