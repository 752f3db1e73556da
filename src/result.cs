/*
 * Carries the winning team index and each team's player results to ResultScreen.
 */
using UnityEngine;

public class result {
    
    public int winnerTeam;
    public playerResult[] Team0Players;
    public playerResult[] Team1Players;
}
