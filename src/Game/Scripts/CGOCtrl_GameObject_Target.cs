using UnityEngine;

//模型节点上的标记组件
public class CGOCtrl_GameObject_Target : MonoBehaviour
{
}
