using UnityEngine;

/// <summary>
/// Attached as a component but has no behaviour; both methods are empty.
/// </summary>
public class TrackBackgroundUI : MonoBehaviour {

    // Use this for initialization
    void Start ()
    {
    
    }
	
	// Update is called once per frame
	void Update ()
    {
	
	}
}
