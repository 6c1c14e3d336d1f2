/// <summary>
/// Says which part of a frame the user is dragging: one of four edges, one of four corners, or the
/// whole frame when it is moved without resizing.
/// </summary>
public enum RectTransformType
{
    /// <summary>
    /// Рамка потянута за верхнюю границу
    /// </summary>
    TOP,

    /// <summary>
    /// Рамка потянута за нижнюю границу 
    /// </summary>
    BOTTOM,

    /// <summary>
    /// Рамка потянута за левую границу
    /// </summary>
    LEFT,

    /// <summary>
    /// Рамка потянута за правую границу
    /// </summary>
    RIGHT,

    /// <summary>
    /// Рамка потянута за левый верхний угол
    /// </summary>
    TOP_LEFT,

    /// <summary>
    /// Рамка потянута за правый верхний угол
    /// </summary>
    TOP_RIGHT,

    /// <summary>
    /// Рамка потянута за левый нижний угол
    /// </summary>
    BOTTOM_LEFT,

    /// <summary>
    /// Рамка потянута за правый нижний угол
    /// </summary>
    BOTTOM_RIGHT,

    /// <summary>
    /// Рамка двигается
    /// </summary>
    FULL_MOVING,
}
