-- Example texts for the example site, in sections (Type) Common and Home.
REPLACE INTO S00_Languages (KeyCode, Type, SimplifiedChinese, TraditionalChinese, English) VALUES
  ('Title', 'Common', '后台管理', '後台管理', 'Back office'),
  ('Welcome', 'Home', '欢迎使用', '歡迎使用', 'Welcome');
