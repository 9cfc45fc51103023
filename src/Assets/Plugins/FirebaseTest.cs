/*
 * Points Firebase at the database URL set in the inspector on start, then writes a fixed string to
 * Notice2/1 whenever SetData is called.
 */
using UnityEngine;
using Firebase.Database;
using Firebase.Unity.Editor;

public class FirebaseTest : MonoBehaviour {
    public string dBURL;
    DatabaseReference reference;

    // Use this for initialization
    void Start()
    {
        Debug.Log(dBURL);
        // Set before the next line takes the root reference, so that reference targets this URL.
        FirebaseEditorExtensions.SetEditorDatabaseUrl(Firebase.FirebaseApp.DefaultInstance,dBURL);
        reference = FirebaseDatabase.DefaultInstance.RootReference;
    }
	
    // Update is called once per frame
    void Update()
    {
	
    }
    public void SetData()
    {
        Debug.Log("데이터 입력을 시도합니다..");
        string value = "kkk222";
        // Start must run first to set reference; the write is not awaited.
        reference.Child("Notice2").Child("1").SetValueAsync(value);
    }
}
