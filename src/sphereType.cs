// Which group of spheres CharactersHolder.unlockNextSphere unlocks from.
public enum sphereType
{
	ranks,
	secrets
}
