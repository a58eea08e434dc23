/*
 * Declares an empty MonoBehaviour component with no fields or methods of its own.
 */
using System;
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Rendering;
using UnityEngine.SceneManagement;
using Random = UnityEngine.Random;

public class MantisLODEditorStandard : MonoBehaviour
{

}
