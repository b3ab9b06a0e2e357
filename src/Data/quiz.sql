CREATE TABLE quiz_questions (
	id INTEGER PRIMARY KEY,
	question TEXT NOT NULL,
	right_answer TEXT NOT NULL,
	wrong_answer1 TEXT NOT NULL,
	wrong_answer2 TEXT NOT NULL
);

INSERT INTO quiz_questions (question, right_answer, wrong_answer1, wrong_answer2) VALUES
('What does WADA stand for?', 'World Anti-Doping Agency', 'World Athletics Data Archive', 'Worldwide Athlete Diet Association'),
('Who is responsible for what is in an athlete''s body?', 'The athlete', 'The coach', 'The team doctor'),
('What does EPO raise in the blood?', 'The number of red blood cells', 'The sugar level', 'The number of white blood cells'),
('Anabolic steroids can damage which organ?', 'The liver', 'The eyes only', 'No organ at all'),
('What can stimulants like amphetamine hide?', 'Warning signs of exhaustion', 'Muscle growth', 'Bad eyesight'),
('Where can athletes check if a medicine is banned?', 'On the Prohibited List', 'On the medicine''s price tag', 'On a sports forum'),
('Who may be tested for doping?', 'Any athlete, at any time', 'Only the winners', 'Only professionals'),
('What is a Therapeutic Use Exemption?', 'Permission to use a needed medicine', 'A free doping test', 'A ban from training'),
('What happens after a positive doping test?', 'The athlete can be banned', 'Nothing at all', 'The athlete gets a medal'),
('Missing a doping test without reason counts as?', 'A rule violation', 'A day off', 'A personal best'),
('Which of these can contain banned substances?', 'Food supplements', 'Tap water', 'Fresh fruit'),
('What is the best way to improve performance?', 'Training, rest and good food', 'Taking pills before a race', 'Skipping sleep'),
('Why are narcotics banned in sport?', 'They hide pain and risk injury', 'They make you slower', 'They are too expensive'),
('How long can doping samples be kept and re-tested?', 'Up to ten years', 'One day', 'They are never kept');
