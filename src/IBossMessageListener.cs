/// <summary>
/// Receives the messages that boss cutscenes send (CutSceneOps.SendBossMessage).
/// </summary>
public interface IBossMessageListener
{
	void SendMessage(eBossMessage message);
}
