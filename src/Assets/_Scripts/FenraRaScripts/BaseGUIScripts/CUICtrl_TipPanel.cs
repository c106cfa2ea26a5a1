/*
 * Tip dialog that shows a fixed message saying a new version finished downloading, plus the given
 * install path. Its button destroys the whole panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class CUICtrl_TipPanel : CUICtrl_UIPanel
{
    // Use this for initialization
    void Start()
    {
        transform.GetChild(0).FindChild("Button").GetComponent<Button>().onClick.AddListener(OnClickButton);
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void SetErrorInfo(string str)
    {
        transform.GetChild(0).FindChild("Text").GetComponent<Text>().text = "新版本下载完毕，请手动进行安装\n安装包路径:"+str;
    }

    void OnClickButton()
    {
        Destroy(gameObject);
    }
}
