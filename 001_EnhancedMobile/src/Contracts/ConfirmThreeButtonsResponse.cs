namespace Enhanced.Mobile.Contracts
{
    /// <summary>
    /// Which of the three buttons of IUserInteraction.ConfirmThreeButtonsAsync was pressed.
    /// </summary>
    public enum ConfirmThreeButtonsResponse
    {
        Positive,
        Negative,
        Neutral
    }
}
