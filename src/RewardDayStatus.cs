/// <summary>
/// Six reward-day states, combining the day's position in time with delivery.
/// </summary>
public enum RewardDayStatus
{
    Future,
    Today_RewardWasNotDelivered,
    Today_RewardWasDelivered,
    Past_SessionTrue_RewardWasNotDelivered,
    Past_SessionTrue_RewardWasDelivered,
    Past_SessionFalse
}
