/*
 * In demo builds, when m_DisableIAPInDemoBuild is set, Awake redirects m_Button's callback target
 * from whatever script it had to m_FacebookTarget.
 */
using UnityEngine;

public class HangarExtrasButtonSwitcher : MonoBehaviour
{
    public UIButton m_Button;
    public MonoBehaviour m_FacebookTarget;
    public bool m_DisableIAPInDemoBuild = true;
    
    private void Awake()
    {
        if (m_DisableIAPInDemoBuild)
        {
            if (GameManager.Instance.m_IsDemoBuild)
            {
                SwitchButtonScript();
            }
        }
    }
    
    private void SwitchButtonScript()
    {
        m_Button.scriptWithMethodToInvoke = m_FacebookTarget;
    }
}
