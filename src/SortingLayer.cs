/*
 * Keeps the sorting layer name and order of every Renderer on this GameObject equal to two
 * inspector values. The values are applied on Awake and on every inspector edit, in edit mode as
 * well as play mode.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(Renderer))]
public class SortingLayer : MonoBehaviour
{
    [SerializeField] private int orderInLayer;
    
    [SerializeField]
    [SortingLayer]
	private string layerName="Default";

    Renderer _renderer;
 
    void Awake()
    {
        LayerName = layerName;
        OrderInLayer = orderInLayer;
    }

    void OnValidate()
	{ 
		LayerName = layerName;
		OrderInLayer = orderInLayer;
	}

    #region Property_Accesser

    public string LayerName
    {
        get
        {
            return layerName;
        }
        set
        {
            layerName = value;
            // Covers all Renderers on this GameObject but not its children; RequireComponent
            // guarantees at least one.
            foreach (var r in GetComponents<Renderer>())
            {
                r.sortingLayerName = layerName;
            }
        }
    }

    
    public int OrderInLayer
    {
        get
        {
            return orderInLayer;
        }
        set
        {
            orderInLayer = value;
            foreach(var r in GetComponents<Renderer>())
            {
                r.sortingOrder = orderInLayer;
            }
        }
    }

    #endregion
}
