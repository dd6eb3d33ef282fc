//人物身上的角色模型（模型放在 Human.bodys 下，模型上带 HumanAnimation）
public class HumanCharactor : CharactersManager
{
}
