/*
 * Keeps a text log shown in an input field. Print puts each new line on top of the full history,
 * and the static I, set in Awake, lets any script reach it once Awake has run.
 */
using UnityEngine;
using UnityEngine.UI;

public class M_Response : MonoBehaviour
{
    public InputField responseInputField;
    public string responseString;

    public static M_Response I;

    public void Print(string addString)
    {
        responseString = addString + "\n" + responseString;
        responseInputField.text = responseString;
    }

    void Awake()
    {
        I = this;
    }
}
