using UnityEngine;

/// <summary>
/// Put on each puzzle prefab; SpawnPair reads levelTime as that puzzle's countdown in seconds.
/// </summary>
public class PrefabTimer : MonoBehaviour
{
    public float levelTime = 30;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
