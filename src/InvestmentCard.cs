using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The investment cards of the game; a card id from the game server indexes investmentcard.
/// </summary>
public class InvestmentCard : MonoBehaviour
{
    [System.Serializable]
    public class Investment
    {
        public string name;
        public double amount;
    }

    public static InvestmentCard Instance;

    public List<Investment> investmentcard = new List<Investment>();

    void Awake()
    {
        Instance = this;
    }
}
