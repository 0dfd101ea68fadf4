namespace Game.Player {
    /// <summary>
    /// Player jump state関係の処理（現時点でPlayerStateに同じものがあります）
    /// </summary>
    public enum JumpState {
        /// <summary>
        /// onGround is 0, so it is the default value.
        /// </summary>
        onGround,
        preparingJump,
        jump
    }
}
