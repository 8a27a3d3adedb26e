/*
 * Writes each new rule into the window child named KingRules plus the rule number, counting from
 * 1, so the first rule lands in KingRules1.
 */
using UnityEngine;
using UnityEngine.UI;

public class KingRuleManager : MonoBehaviour
{
    public int ruleCount = 0;
    [SerializeField] private GameObject _kingRulesWindow;

    public void SetNewRule(string newRule)
    {
        Debug.Log("Setting new rule");
        ruleCount += 1;
        GameObject newRuleText = _kingRulesWindow.transform.Find("KingRules"+ruleCount).gameObject;
        newRuleText.GetComponent<Text>().text = "Rule " + ruleCount + ": " + newRule;
    }


}
