/// <summary>
/// A weapon slot's state, and whether a weapon is placed in a slot.
/// </summary>
public enum State { empty, used, locked }
