using UnityEngine;
using System;
using UnityEngine.UI;

public class StorePay : MonoBehaviour {


    /// <summary>
    /// Serializable lets Unity show and save these fields in the Inspector.
    /// </summary>
    [Serializable]
    public struct SignInDayStruct
    {
        public GameObject Day;
        public Button SignInButton;
        public GameObject AlreadyImage;
    
    }

    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	    
	}
}
