/*
 * Awake makes poolSize inactive copies of TxtPrefab. SpawnTxt takes the first inactive copy, moves
 * it, sets its text, shows it and starts a coroutine that hides it after showTime seconds. While
 * every copy is showing, further calls show nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

//Shows the points of a kill where it happened for a moment, from a pool of texts
public class KillPointsTxtManager : MonoBehaviour
{
    public Text TxtPrefab;
    public int poolSize = 10;
    public float showTime = 1f;

    List<Text> texts;

    private static KillPointsTxtManager _instance;

    public static KillPointsTxtManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<KillPointsTxtManager>();
            }
            return _instance;
        }
    }

    void Awake()
    {
        texts = new List<Text>();
        for (int i = 0; i < poolSize; i++)
        {
            Text txt = Instantiate(TxtPrefab);
            txt.gameObject.SetActive(false);
            texts.Add(txt);
        }
    }

    public void SpawnTxt(Vector3 position, string text)
    {
        foreach (Text txt in texts)
        {
            // activeSelf serves as the busy flag: a copy is free once Hide has turned it off.
            if (!txt.gameObject.activeSelf)
            {
                txt.transform.position = position;
                txt.text = text;
                txt.gameObject.SetActive(true);
                StartCoroutine(Hide(txt));
                return;
            }
        }
    }

    IEnumerator Hide(Text txt)
    {
        yield return new WaitForSeconds(showTime);
        txt.gameObject.SetActive(false);
    }
}
