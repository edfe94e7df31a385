/// <summary>
/// Defines three procedure states as enum values: None, Wait and Received.
/// </summary>
public enum ProcedureState
{
    None,
    Wait,
    Received
}
