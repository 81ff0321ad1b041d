/*
 * Shows the attached renderer only while the parent car's input is past a 0.1 dead zone.
 * Optionally this applies only in the forward direction, which is negative input for player 1 and
 * positive input for others.
 */
using UnityEngine;

public class ToggleRendererEffect : MonoBehaviour {

    public bool toggleOnlyForward;

    private CarBehavior _car;
    private Renderer _renderer;

    private void Start()
    {
        // References are taken in Start, which Unity runs before this object's first Update.
        _car = GetComponentInParent<CarBehavior>();
        _renderer = GetComponent<Renderer>();
    }

    private void Update()
    {
        float input = _car.Input;

        if (toggleOnlyForward)
        {
            if(_car.GetPlayer() == 1)
            {
                if(input < -0.1f)
                {
                    // The state is checked first, so enabled is only written when it actually
                    // changes.
                    if(!_renderer.enabled)
                    {
                        _renderer.enabled = true;
                    }
                }
                else if(_renderer.enabled)
                {
                    _renderer.enabled = false;
                }
            }
            else
            {
                if(input > 0.1f)
                {
                    if(!_renderer.enabled)
                    {
                        _renderer.enabled = true;
                    }
                }
                else if(_renderer.enabled)
                {
                    _renderer.enabled = false;
                }
            }
        }
        else
        {
            // Without forward-only mode, either direction past 0.1 shows the renderer; input of
            // exactly ±0.1 counts as idle.
            if(input < -0.1f || input > 0.1f)
            {
                if(!_renderer.enabled)
                {
                    _renderer.enabled = true;
                }
            }
            else if(_renderer.enabled)
            {
                _renderer.enabled = false;
            }
        }
    }
}
