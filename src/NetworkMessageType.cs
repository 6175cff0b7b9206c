namespace ZenreZo
{
  public  enum NetworkMessageType
    {
        LoadAvatar,
        PlayerData,
        Ability
    }
}
