/*
 * Once at Start, applies the sorting order and material render queue values set in the inspector
 * to this object's Renderer. Zero means keep the current value, so zero itself can't be forced.
 */
using UnityEngine;

public class GameobjectFixer : MonoBehaviour
{
    public int sortingOrder = 0;
    public int renderQueue = 0;

    public int pSysSortingOrder = 0;
    public int pSysRenderQueue = 0;

    Renderer _renderer;
    ParticleSystem psys;

    // Start is called before the first frame update
    void Start()
    {
        _renderer = GetComponent<Renderer>();
        psys = GetComponent<ParticleSystem>();

        setValues();
    }

    void setValues() {
        if(_renderer) {
            if(sortingOrder != 0) {
                _renderer.sortingOrder = sortingOrder;
            }

            if(renderQueue != 0) {
                foreach(Material m in _renderer.materials) {
                    m.renderQueue = renderQueue;
                }
            }
        }

        if(psys) {
            if(pSysSortingOrder != 0) {
                // A ParticleSystem's renderer is this same object's Renderer, so particle values
                // set here override the ones set above.
                psys.GetComponent<Renderer>().sortingOrder = pSysSortingOrder;
            }

            if(pSysRenderQueue != 0) {
                foreach(Material m in psys.GetComponent<Renderer>().materials) {
                    m.renderQueue = pSysRenderQueue;
                }
            }
        }
    }


}
