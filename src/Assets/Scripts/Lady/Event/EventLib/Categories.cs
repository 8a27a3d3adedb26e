using System.Collections.Generic;
using Mirror;

using UnityEngine;

/// <summary>
/// Keeps the state of a categories round: used categories, given answers in order, and who answered
/// last.
/// </summary>
public class Categories : NetworkBehaviour
{
    List<string> categoryRegistry = new List<string>();
    List<string> answerList = new List<string>();
    uint lastPlayer;

    // Function to register category for currentplayer
    public void RegisterCategory(string category)
    {
        // Check if category is used
        if (categoryRegistry.Contains(category))
        {
            Debug.Log("Should have gotten a warning");
        }
        else
        {
            // A repeated category is only logged and never added twice.
            categoryRegistry.Add(category);
        }

    }

    // Function to register answers in the category event
    // Returns whether answer was accepted
    public bool RegisterAnswer(string answer)
    {
        // Check if answer is used
        if (answerList.Contains(answer))
        {
            // The comparison is exact and case-sensitive, so answers differing only in case both
            // count as new.
            return false;
        }
        else
        {
            answerList.Add(answer);
            return true;
        }
    }

    // Function to register who gave the last answer
    public void RegisterLastPlayer(uint netId)
    {
        lastPlayer = netId;
    }

    // Function to clear answers and categories registry
    public void ClearAnswers()
    {
        // lastPlayer is not cleared here and keeps its previous value.
        categoryRegistry.Clear();
        answerList.Clear();
    }

    // Function to get the whole answer list
    public List<string> GetAnswerList()
    {
        // Returns the live list, so answers added later also show up in a list already handed out.
        return answerList;
    }

    // Function to get the answer list amount
    public int GetAnswerListAmount()
    {
        return answerList.Count;
    }

    // Function to get the last answer given
    public string GetLastAnswer()
    {
        if (answerList.Count > 0)
        {
            return answerList[answerList.Count - 1];
        } else
        {
            // Shown in the categories progress text before anyone has answered.
            return "First Answer";
        }
        
    }

    // Function to get the last player
    public uint GetLastPlayer()
    {
        return lastPlayer;
    }
}
