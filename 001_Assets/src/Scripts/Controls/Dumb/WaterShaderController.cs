/*
 * Feeds the wave settings and a shared clock into the ocean material every frame. It also moves
 * each buoyancy object to the ocean's height plus a cosine wave of its world X and Z, so the
 * objects ride the global wave.
 */
using UnityEngine;
using System.Collections.Generic;

public class WaterShaderController : MonoBehaviour {
    private GameObject ocean;
    public float globalWaveFrequency;
    public float globalWaveHeight;

    public float localWaveFrequency;
    public float localWaveHeight;

    public List<GameObject> buoyancyObjects;
    Vector3[] originalVerts;

    void Awake() {
        ocean = gameObject;
    }

    // Use this for initialization
    void Start() {
    }

    float GetTime() {
        return Time.timeSinceLevelLoad;
    }

    float DisplacementAtWorldPosition(Vector3 worldPos) {
        // With height 0.5, frequency 0.1, x+z of 10 and time 0, this gives 0.5·cos(1) ≈ 0.27 above
        // the ocean's origin.
        return globalWaveHeight * Mathf.Cos(globalWaveFrequency * (worldPos.x + worldPos.z) + GetTime());
    }

    void SyncToWater(GameObject go) {
        Vector3 buoyancyObjectPosition = go.transform.position;
        buoyancyObjectPosition.y = ocean.transform.position.y;
        buoyancyObjectPosition.y += DisplacementAtWorldPosition(go.transform.position);
        go.transform.position = buoyancyObjectPosition;
    }

    void Update() {
        renderer.material.SetFloat("_GlobalWaveFrequence", globalWaveFrequency);
        renderer.material.SetFloat("_GlobalWaveHeight", globalWaveHeight);

        renderer.material.SetFloat("_LocalWaveFrequence", localWaveFrequency);
        renderer.material.SetFloat("_LocalWaveHeight", localWaveHeight);

        // Uses the same clock as DisplacementAtWorldPosition, so the shader and SyncToWater share
        // one time base.
        renderer.material.SetFloat("_CTime", GetTime());

        buoyancyObjects.ForEach(bo => { SyncToWater(bo); });
    }
}
