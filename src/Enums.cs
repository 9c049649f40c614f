/// <summary>
/// Enumerations shared across the game. LanguageType's order is the index into the per-language
/// font, font-size and translation arrays.
/// </summary>
public enum LanguageType { english, korean, japanese, chinese }

public enum SceneTransitionStatus { shown, hidden }

public enum PlaySceneState { play }

public enum DDBLogType { mission }

public enum ResultType { Wait, Clear, Failed, Timeover }

public enum UpgradeType { hp, dashRange, dashCount, attack, attackRadius, magnet }

public enum CharacterState { idle, ceremony }

public enum EquipmentType { costume, weapon }
