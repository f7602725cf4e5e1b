// Stand-in for the NGUI widget library: ExampleDragDropItem, the drag-and-drop example item (no dragging here).
using UnityEngine;

public class ExampleDragDropItem : MonoBehaviour
{
}
