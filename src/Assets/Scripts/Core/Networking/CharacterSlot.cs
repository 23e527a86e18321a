public enum CharacterSlot
{
    Head,
    Body,
    Legs,
    NUM
}
