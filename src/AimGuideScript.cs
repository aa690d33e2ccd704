/*
 * Holds an aim line renderer and target object, which Deactivate destroys; Start and Update do
 * nothing.
 */
using System;
using System.Runtime;
using UnityEngine;

public class AimGuideScript : MonoBehaviour
{
    private LineRenderer aimLine;
    private GameObject aimTarget;
    public Color lineColor;
	
    void Start()
    {
    }
	
    void Update()
    {

    }
	

    public void Deactivate()
    {
        UnityEngine.Object.Destroy(this.aimLine);
        UnityEngine.Object.Destroy(this.aimTarget);
    }
}
