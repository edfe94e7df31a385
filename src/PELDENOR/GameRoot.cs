/*
 * An empty MonoBehaviour in the PELDENOR namespace, with no members.
 */
using UnityEngine;

namespace PELDENOR
{
    public class GameRoot : MonoBehaviour
    {
    }
}
