// The commands one client sends the others; SyncCommandManager applies them.
public enum SyncCommand
{
	MoveUnit,
	CreateShot,
	DestroyShot,
	CreateEnemy,
	DestroyEnemy,
	CreateEnemyShot,
	DestroyEnemyShot,
	CreateEffect,
	IncreaseEnemyDamageCount,
	ModifyEnemyState,
	RequestPlayerState,
	CreateItem,
	DestroyItem,
	EnableEnemyRoot,
	VibrateScreen,
}
