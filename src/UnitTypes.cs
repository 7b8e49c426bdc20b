// The kinds of unit; each value indexes UnitManager's prefab list of its kind.
public enum ShotType { Bomber, Blast, Laser, Lightning }
public enum EnemyType { Small, Large }
public enum EnemyShotType { Normal }
public enum EffectType { EnemyDamaged }
public enum ItemType { Fever }
