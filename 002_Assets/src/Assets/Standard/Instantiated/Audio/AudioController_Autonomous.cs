/*
 * Empty class with no members or behavior; it only declares the type name.
 */
#pragma warning disable 0219
#pragma warning disable 0168
#pragma warning disable 0414

public class AudioController_Autonomous
{
}
