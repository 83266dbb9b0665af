/// <summary>
/// An action whose effect on the scene is stored and applied again when its level loads.
/// </summary>
public interface IHasAtomicEffect
{
	void ApplyEffect();
}
