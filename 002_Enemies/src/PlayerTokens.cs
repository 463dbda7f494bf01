/// <summary>
/// Event type with no members of its own; all behaviour comes from BaseEvent.
/// </summary>
public class PlayerTokens : BaseEvent {
	
}
