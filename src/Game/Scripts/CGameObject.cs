/// <summary>
/// Abstract class holding only a private uint id, with no accessor or behavior.
/// </summary>
public abstract class CGameObject
{
	private uint m_un32Id;
}
